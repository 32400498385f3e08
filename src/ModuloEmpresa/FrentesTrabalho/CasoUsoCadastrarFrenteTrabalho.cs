/*
 * Registers a new work front, with the identity either generated by the repository or supplied in
 * the command. Each path rejects a name already in use, and the supplied-identity path also
 * rejects an existing identity. Both paths then converge on a private Handle that builds the
 * FrenteTrabalho, adds it within a unit of work and returns FrenteTrabalhoCadastrada. The
 * request's two permission values are mapped into the model's enums by name through the Atributos
 * struct.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.FrentesTrabalho
{
   internal sealed class CasoUsoCadastrarFrenteTrabalho : CommandHandler<CadastrarFrenteTrabalho>,
                                                          CommandHandler<CadastrarFrenteTrabalhoComIdentidade>
   {
      private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
      private readonly UnitOfWorkFactory unitOfWorkFactory;

      public CasoUsoCadastrarFrenteTrabalho(RepositorioFrenteTrabalho repositorioFrenteTrabalho,
                                            UnitOfWorkFactory unitOfWorkFactory)
      {
         this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
         this.unitOfWorkFactory = unitOfWorkFactory;
      }

      public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrenteTrabalho request,
                                                          CancellationToken cancellationToken)
      {
         var nome = new NomeEntidade(request.Nome);
         // The name is checked with its own NomeEntidade, and Atributos later builds a second one
         // from the same text.
         var nomeFoiEncontrado = await repositorioFrenteTrabalho.NomeExiste(nome, cancellationToken).NoSync();
         if (nomeFoiEncontrado)
            return Resultado.Evento(new NomeFrenteTrabalhoJaExiste(request.Nome));

         // Atributos is built before CriarNovaIdentidade is called, so a permission value that
         // fails to parse throws before any identity is requested.
         var atributos = new Atributos(request.Nome,
                                       request.PermissaoPlanejamento.ToString(),
                                       request.PermissaoVisualizacaoPlanejamento.ToString());

         var identidade = await repositorioFrenteTrabalho.CriarNovaIdentidade(cancellationToken).NoSync();
         return await Handle(identidade, atributos, request, cancellationToken).NoSync();
      }

      public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrenteTrabalhoComIdentidade request,
                                                          CancellationToken cancellationToken)
      {
         var nome = new NomeEntidade(request.Nome);
         // As in the other overload, the name check comes first, so a taken name is reported even
         // when the identity also exists.
         var nomeFoiEncontrado = await repositorioFrenteTrabalho.NomeExiste(nome, cancellationToken).NoSync();
         if (nomeFoiEncontrado)
            return Resultado.Evento(new NomeFrenteTrabalhoJaExiste(request.Nome));

         var identidade = new IdentidadeFrenteTrabalho(request.Identidade);
         var identidadeEncontrada = await repositorioFrenteTrabalho.Existe(identidade, cancellationToken).NoSync();
         if (identidadeEncontrada)
            return Resultado.Evento(new IdentidadeFrenteTrabalhoJaExiste(request.Identidade));

         // Here the permissions are parsed only after both checks, so a conflict event is returned
         // before any parse failure can throw.
         var atributos = new Atributos(request.Nome,
                                       request.PermissaoPlanejamento.ToString(),
                                       request.PermissaoVisualizacaoPlanejamento.ToString());
         // The with-identity request is passed as the CadastrarFrenteTrabalho parameter, and
         // Handle reads only its two permission fields.
         return await Handle(identidade, atributos, request, cancellationToken).NoSync();
      }

      private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFrenteTrabalho identidade, Atributos atributos,
                                                           CadastrarFrenteTrabalho request,
                                                           CancellationToken cancellationToken)
      {
         var frenteTrabalho = new FrenteTrabalho(identidade,
                                                 atributos.Nome,
                                                 atributos.PermissaoPlanejamento,
                                                 atributos.PermissaoVisualizacaoPlanejamento);

         using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
         {
            await unitOfWork.Begin().NoSync();
            await repositorioFrenteTrabalho.Adicionar(frenteTrabalho, unitOfWork.Context).NoSync();
            unitOfWork.Commit();
         }

         // The event echoes the permissions as given in the request, not the parsed model values,
         // while the identity and name come from the entity.
         return Resultado.Evento(new FrenteTrabalhoCadastrada(frenteTrabalho.Identidade.Valor,
                                                              frenteTrabalho.Nome.Valor,
                                                              request.PermissaoPlanejamento,
                                                              request.PermissaoVisualizacaoPlanejamento));
      }

      /// <summary>
      /// Holds the request data converted to model types, so the FrenteTrabalho constructor
      /// receives NomeEntidade and the model permission enums.
      /// </summary>
      private readonly struct Atributos
      {
         public readonly NomeEntidade Nome;
         public readonly PermissaoPlanejamento PermissaoPlanejamento;
         public readonly PermissaoVisualizacaoPlanejamento PermissaoVisualizacaoPlanejamento;

         public Atributos(string nome, string permissaoPlanejamento, string permissaoVisualizacaoPlanejamento)
         {
            Nome = new NomeEntidade(nome);
            // Each permission arrives as text from ToString and is parsed by member name into the
            // model enum, so the request and model enums must share member names. A name missing
            // from the target enum makes Enum.Parse throw ArgumentException.
            PermissaoPlanejamento =
               (PermissaoPlanejamento)Enum.Parse(typeof(PermissaoPlanejamento), permissaoPlanejamento);
            PermissaoVisualizacaoPlanejamento =
               (PermissaoVisualizacaoPlanejamento)Enum.Parse(typeof(PermissaoVisualizacaoPlanejamento),
                                                             permissaoVisualizacaoPlanejamento);
         }
      }
   }
}
