/*
 * Renames a stored company by restoring the aggregate by identity, letting it apply the new name,
 * and checking that the name is not already in use. Only after those steps does it save the
 * aggregate inside a unit of work. Outcomes are returned as events rather than thrown, and the
 * aggregate's own events are used only to detect that nothing changed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Empresas
{
   internal sealed class CasoUsoAlterarNomeEmpresa : CommandHandler<AlterarNomeEmpresa>
   {
      private readonly RepositorioEmpresa repositorioEmpresa;
      private readonly UnitOfWorkFactory unitOfWorkFactory;

      public CasoUsoAlterarNomeEmpresa(RepositorioEmpresa repositorioEmpresa,
                                       UnitOfWorkFactory unitOfWorkFactory)
      {
         this.repositorioEmpresa = repositorioEmpresa;
         this.unitOfWorkFactory = unitOfWorkFactory;
      }

      public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeEmpresa request,
                                                          CancellationToken cancellationToken)
      {
         var empresa = await repositorioEmpresa.Restaurar(new IdentidadeEmpresa(request.Identidade), cancellationToken).NoSync();

         if (empresa == null)
            return Resultado.Evento(new EmpresaNaoEncontrada(request.Identidade));
         var nomeEntidade = new NomeEntidade(request.NovoNome);
         var eventos = empresa.AlterarNome(nomeEntidade);
         // This check comes before the uniqueness query, so submitting the unchanged name returns
         // no event and never reaches NomeExiste.
         if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
            return Resultado.NenhumEvento;
         // The aggregate has already been renamed in memory at this point, but on a duplicate it
         // is returned without calling Salvar, so nothing is persisted.
         if (await repositorioEmpresa.NomeExiste(nomeEntidade, cancellationToken).NoSync())
            return Resultado.Evento(new NomeEmpresaJaExiste(nomeEntidade.Valor));

         using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
         {
            await unitOfWork.Begin().NoSync();
            await repositorioEmpresa.Salvar(empresa, unitOfWork.Context).NoSync();
            unitOfWork.Commit();
         }

         // The success event carries the raw request name, not nomeEntidade.Valor.
         return Resultado.Evento(new NomeEmpresaAlterado(request.Identidade, request.NovoNome));
      }
   }
}
