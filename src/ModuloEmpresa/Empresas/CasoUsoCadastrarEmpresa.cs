/*
 * Registers a new company from either of two commands, one where the repository generates the
 * identity and one where the caller supplies it. Both paths first reject a name already in use,
 * and the supplied-identity path also rejects an identity already stored. Both then share a
 * private Handle that builds the Empresa, adds it inside a unit of work and reports
 * EmpresaCadastrada. Validation failures come back as events, not exceptions.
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
   internal sealed class CasoUsoCadastrarEmpresa : CommandHandler<CadastrarEmpresa>,
                                                   CommandHandler<CadastrarEmpresaComIdentidade>
   {
      private readonly RepositorioEmpresa repositorioEmpresa;
      private readonly UnitOfWorkFactory unitOfWorkFactory;

      public CasoUsoCadastrarEmpresa(RepositorioEmpresa repositorioEmpresa,
                                     UnitOfWorkFactory unitOfWorkFactory)
      {
         this.repositorioEmpresa = repositorioEmpresa;
         this.unitOfWorkFactory = unitOfWorkFactory;
      }

      public async Task<IEnumerable<EventMessage>> Handle(CadastrarEmpresa request,
                                                          CancellationToken cancellationToken)
      {
         var atributos = new Atributos(request.Nome);
         // PreValidacao returns null when the name is free and a one-event result otherwise, so
         // any non-null value means stop and return it.
         var erros = await PreValidacao(atributos, cancellationToken).NoSync();
         if (erros != null)
            return erros;
         // A new identity is requested only after validation passes, so none is requested for a
         // rejected name.
         var identidade = await repositorioEmpresa.CriarNovaIdentidade(cancellationToken).NoSync();
         return await Handle(identidade, atributos, cancellationToken).NoSync();
      }

      public async Task<IEnumerable<EventMessage>> Handle(CadastrarEmpresaComIdentidade request,
                                                          CancellationToken cancellationToken)
      {
         var atributos = new Atributos(request.Nome);
         // The name is checked before the identity, so when both are taken the caller sees
         // NomeEmpresaJaExiste.
         var erros = await PreValidacao(atributos, cancellationToken).NoSync();
         if (erros != null)
            return erros;
         var identidade = new IdentidadeEmpresa(request.Identidade);
         var identidadeEncontrada = await repositorioEmpresa.Existe(identidade, cancellationToken).NoSync();
         if (identidadeEncontrada)
            return Resultado.Evento(new IdentidadeEmpresaJaExiste(request.Identidade));
         return await Handle(identidade, atributos, cancellationToken).NoSync();
      }

      private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos,
                                                                 CancellationToken cancellationToken)
      {
         var nomeFoiEncontrado = await repositorioEmpresa.NomeExiste(atributos.Nome, cancellationToken).NoSync();
         if (nomeFoiEncontrado)
            return Resultado.Evento(new NomeEmpresaJaExiste(atributos.Nome.Valor));

         return null;
      }

      private async Task<IEnumerable<EventMessage>> Handle(IdentidadeEmpresa identidade,
                                                           Atributos atributos,
                                                           CancellationToken cancellationToken)
      {
         var empresa = new Empresa(identidade, atributos.Nome);
         using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
         {
            await unitOfWork.Begin().NoSync();
            await repositorioEmpresa.Adicionar(empresa, unitOfWork.Context).NoSync();
            unitOfWork.Commit();
         }

         // The event reads the identity and name back from the created entity rather than from the
         // request.
         return Resultado.Evento(new EmpresaCadastrada(empresa.Identidade.Valor, empresa.Nome.Valor));
      }

      /// <summary>
      /// Builds the NomeEntidade once, so the same value object is used for the uniqueness check
      /// and for constructing the Empresa.
      /// </summary>
      private readonly struct Atributos
      {
         public readonly NomeEntidade Nome;

         public Atributos(string nome) => Nome = new NomeEntidade(nome);
      }
   }
}
