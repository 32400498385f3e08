/*
 * Removes a work front only when it exists and nothing references it. The entity is restored
 * first, then a query sent through the bus totals its references. Only with a total of zero is it
 * removed inside a unit of work, returning FrenteTrabalhoDescadastrada, while the other cases
 * return an event explaining the refusal.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.FrentesTrabalho
{
   internal sealed class CasoUsoDescadastrarFrenteTrabalho : CommandHandler<DescadastrarFrenteTrabalho>
   {
      private readonly Bus bus;
      private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
      private readonly UnitOfWorkFactory unitOfWorkFactory;

      public CasoUsoDescadastrarFrenteTrabalho(Bus bus,
                                               RepositorioFrenteTrabalho repositorioFrenteTrabalho,
                                               UnitOfWorkFactory unitOfWorkFactory)
      {
         this.bus = bus;
         this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
         this.unitOfWorkFactory = unitOfWorkFactory;
      }

      public async Task<IEnumerable<EventMessage>> Handle(DescadastrarFrenteTrabalho request,
                                                          CancellationToken cancellationToken)
      {
         var identidade = new IdentidadeFrenteTrabalho(request.Identidade);
         var frenteTrabalho = await repositorioFrenteTrabalho.Restaurar(identidade, cancellationToken).NoSync();
         // This check comes before the reference query, so an unknown identity reports
         // FrenteTrabalhoNaoEncontrada without querying references.
         if (frenteTrabalho == null)
            return Resultado.Evento(new FrenteTrabalhoNaoEncontrada(request.Identidade));

         var referenciasFrenteTrabalho = await CalcularReferenciasFrenteTrabalho(identidade, cancellationToken).NoSync();
         // Any positive total blocks removal; for example, a total of 1 returns
         // NaoPermitidoDescadastrarFrenteTrabalhoComSubordinados and leaves the entity stored.
         if (referenciasFrenteTrabalho.Total > 0)
            return Resultado.Evento(new NaoPermitidoDescadastrarFrenteTrabalhoComSubordinados(identidade.Valor));

         // Restoring the entity and the reference query both happen outside the unit of work, and
         // only the removal runs inside it.
         using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
         {
            await unitOfWork.Begin().NoSync();
            await repositorioFrenteTrabalho.Remover(frenteTrabalho, unitOfWork.Context).NoSync();
            unitOfWork.Commit();
         }

         return Resultado.Evento(new FrenteTrabalhoDescadastrada(request.Identidade));
      }

      /// <summary>
      /// Sends ObterSomaReferenciasFrenteTrabalho with the raw identity value and returns the bus
      /// task directly, so the caller's await is the only one.
      /// </summary>
      private Task<Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Dados.SomaReferenciasFrenteTrabalho>
         CalcularReferenciasFrenteTrabalho(
            IdentidadeFrenteTrabalho identidade, CancellationToken cancellationToken)
         => bus.Send(new ObterSomaReferenciasFrenteTrabalho(identidade.Valor), cancellationToken);
   }
}
